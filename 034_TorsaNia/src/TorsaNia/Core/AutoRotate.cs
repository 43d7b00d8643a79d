/*
 * Judges a page's orientation from recognized text and rotates or converts image files through a
 * native library. score sorts each whitespace-separated word into counters by length and regex
 * class. rotateDecision turns those counters into a result code, and GetRotationAngleFromResult
 * maps the code to degrees. The Rotate methods and SaveBmpToFinalFormat call native exports and
 * then treat a missing or empty output file as failure. Patterns and thresholds live in static
 * fields shared by every caller.
 */
using System;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.IO;

namespace TorsaNia.Core
{
	internal class AutoRotate
	{
	  /// <summary>
	  /// A word is tested against these patterns first, and a match on any one of them counts it as
	  /// good (sc1).
	  /// </summary>
	  public static Regex [] _good;
	  public static Regex [] _ok;
	  public static Regex [] _bad;

	  static AutoRotate()
	  {
		  _good = new Regex[3];
		  _good[0] = new Regex(@"^[(]?[""]?[a-zA-Z][a-z]*[""]?[)]?[.,:]?$"); // Initial Caps
		  _good[1] = new Regex(@"^[(]?[""]?[A-Z]*[""]?[)]?[.,:]?$"); // Caps
		  _good[2] = new Regex(@"^[0-9/]*[.,/]?[0-9/]*[""']?$"); // Number
		  _ok = new Regex[2];
		  _ok[0] = new Regex(@"^[(]?[""]?[a-zA-Z0-9]*['-]?[a-zA-Z0-9]*[""]?[)]?[.,:]?$"); // Looser constraint
		  _ok[1] = new Regex(@"^[0-9.,]*$"); // Looser Number
		  _bad = new Regex[1];
		  // This pattern is unanchored and may match zero characters, so IsMatch returns true for
		  // any string.
		  _bad[0] = new Regex(@"[^a-zA-Z0-9]*");
	  }

	  /// <summary>
	  /// score sets _minLength, and rotateDecision sets the factors and minimums, on every call
	  /// just before using them, so values assigned from outside do not survive into a decision.
	  /// </summary>
	  public static int _minLength;
	  public static double _factor1;
	  public static double _factor2;
	  public static double _factor3;
	  public static int _min1;
	  public static int _min2;
	  public static int _min3;

	  // Leptonica routines

	  [DllImport("welsaveximage.dll")]
	  private static extern int leptonicaRotateGroup4(string f1, string f2, int r);

	  [DllImport("welsaveximage.dll")]
	  private static extern int leptonicaRotateBMP(string f1, string f2, int r);

	  [DllImport("welsaveximage.dll")]
	  private static extern int leptonicaRotateJPEG(string f1, string f2, int r);

	  [DllImport("welsaveximage.dll")]
	  private static extern int leptonicaSaveBMPAsGroup4TIFF(string f1, string f2);

	  [DllImport("welsaveximage.dll")]
	  private static extern int leptonicaSaveBMPAsJPEG(string f1, string f2);

	  /// <summary>
	  /// The counters are incremented, never reset, so callers must pass zeros or knowingly
	  /// accumulate over several texts. Example: "Hello WORLD 12/05/2020 it's a" gives "Hello" to
	  /// _good[0], "WORLD" to _good[1] and the date to _good[2], so sc1 rises by 3. "it's" fails
	  /// every _good pattern but matches _ok[0], so sc2 rises by 1. "a" is shorter than 4
	  /// characters, so sc4 rises by 1.
	  /// </summary>
	  public static void score(string S, ref int sc1, ref int sc2, ref int sc3, ref int sc4, ref int sc5, bool debug)
	  {
		// Split with no arguments breaks on any whitespace, and runs of whitespace produce empty
		// entries that the loop skips.
		string [] words = S.Split();

		if (words.Length > 0)
		{
			_minLength = 4;

			bool found;

			for (int i = 0; i < words.Length; i++)
			{
				if (words[i] == "") continue;

				if (words[i].Length >= _minLength)
				{
					found = false;
					for (int j = 0; j < _good.Length; j++)
					{
						if (_good[j].IsMatch(words[i]))
						{
							sc1 = sc1 + 1;
							if (debug) Console.WriteLine("Good word : " + words[i]);
							found = true;
							break;
						}
					}

					if (!found)
					{
						for (int j = 0; j < _ok.Length; j++)
						{
							if (_ok[j].IsMatch(words[i]))
							{
								sc2 = sc2 + 1;
								if (debug) Console.WriteLine("OK word : " + words[i]);
								found = true;
								break;
							}
						}
					}

					// Since _bad[0] matches every string, any word that reaches this check lands
					// in sc3, and the sc5 branch below is not reached.
					if (!found)
					{
						for (int j = 0; j < _bad.Length; j++)
						{
							if (_bad[j].IsMatch(words[i]))
							{
								sc3 = sc3 + 1;
								if (debug) Console.WriteLine("BAD word : " + words[i]);
								found = true;
								break;
							}
						}
					}

					if (!found)
					{
						sc5 = sc5 + 1;
						if (debug) Console.WriteLine("INDETERMINATE : " + words[i]);
					}
				}
				else
				{
					sc4 = sc4 + 1;
				}
			}

			if (debug)
			{
				Console.WriteLine("Scores");
				Console.WriteLine("sc1=" + sc1);
				Console.WriteLine("sc2=" + sc2);
				Console.WriteLine("sc3=" + sc3);
				Console.WriteLine("sc4=" + sc4);
				Console.WriteLine("sc5=" + sc5);
			}
		}
	  }

	  /// <summary>
	  /// Returns -1 (no words), 1 (90 degrees), 0 (upright), 2 (upside down) or 3 (undecided). The
	  /// tests run in that order and the first one that passes wins. sc5 matters only in the
	  /// all-zero check.
	  /// </summary>
	  public static int rotateDecision(int sc1, int sc2, int sc3, int sc4, int sc5, bool debug)
	  {
		if (sc1 == 0 && sc2 == 0 && sc3 == 0 && sc4 == 0 && sc5 == 0)
		{
			if (debug)
			{
				Console.WriteLine("No words found");
			}
			return -1;
		}

		_factor1 = 2.0;
		_factor2 = 10.0;
		_factor3 = 1.2;
		_min1 = 3;
		_min2 = 3;
		_min3 = 20;

		double GBR, SGR;

		GBR = 0.0;
		SGR = 0.0;

		// A zero divisor is avoided by falling back to the numerator alone. With sc3 = 0, GBR is
		// sc1, and with sc1 = 0, SGR is sc4.
		if (sc3 == 0) GBR = sc1; else GBR = (double)sc1 / (double)sc3;
		if (sc1 == 0) SGR = sc4; else SGR = (double)sc4 / (double)sc1;

		if (debug)
		{
			Console.WriteLine("GBR=" + GBR);
			Console.WriteLine("SGR=" + SGR);
		}

		// Many short words relative to good words means sideways text, unless there are at least
		// 20 good words with GBR above 2. Example: sc1 = 2, sc3 = 0, sc4 = 25 gives GBR = 2 and
		// SGR = 12.5, so the result is 1.
		if (SGR >= _factor2 && !(sc1 >= _min3 && GBR > _factor1))
		{
			if (debug)
			{
				Console.WriteLine("Image is at 90 degrees");
			}
			return 1;
		}

		// Example: sc1 = 30, sc3 = 5, sc4 = 12 gives GBR = 6 and SGR = 0.4. The sideways test
		// fails and this one passes, so the result is 0.
		if (GBR >= _factor1 && sc1 >= _min1)
		{
			if (debug)
			{
				Console.WriteLine("Image is OK");
			}
			return 0;
		}

		if (GBR <= _factor3 && sc2 >= _min2)
		{
			if (debug)
			{
				Console.WriteLine("Image is Upside Down");
			}
			return 2;
		}

		if (debug)
		{
			Console.WriteLine("Not Sure");
		}
		return 3;
	  }

	  /// <summary>
	  /// Maps 1 to 270, 2 to 180 and 3 to 90. Code 0, -1 and any other value leave the angle at 0.
	  /// </summary>
	  public static int GetRotationAngleFromResult(int rotationResult)
	  {
		int rotateAngle = 0;

		switch (rotationResult)
		{
			case 0:
				break;
			case 1:
				rotateAngle = 270;
				break;
			case 2:
				rotateAngle = 180;
				break;
			case 3:
				rotateAngle = 90;
				break;
		}

		return rotateAngle;
	  }

	  /// <summary>
	  /// An exception from the native call, such as a failure to load the library, is logged when
	  /// debugging and rethrown. The result is checked only for -1 and -2; any other value counts
	  /// as success if the output file exists and is non-empty.
	  /// </summary>
	  public static void RotateJpg(string input, string output, int angle, bool debug)
	  {
		int result;

		try
		{
			result = AutoRotate.leptonicaRotateJPEG(input, output, angle);
			if (debug) { Console.WriteLine("RotateJpg({0}, {1}, {2}) returned {3}", input, output, angle, result); }
		}
		catch (Exception e)
		{
			if (debug) { Console.WriteLine("RotateJpg({0}, {1}, {2}) threw exception {3}", input, output, angle, e.Message); }
			throw e;
		}
		
		if (!CheckFileExists(output) || result == -1 || result == -2)
		{
			string msg = string.Format("RotateJpg({0}, {1}, {2}) failed with result {3}", input, output, angle, result);
			
			if (debug)
			{
				Console.WriteLine(msg);
			}
			
			// Every failure, whether a bad return code or a missing or empty file, surfaces as
			// FileNotFoundException with the output path attached.
			throw new FileNotFoundException(msg, output);
		}
	  }

	  /// <summary>
	  /// Follows the same call, check and throw pattern as RotateJpg, using the Group 4 export.
	  /// </summary>
	  public static void RotateGroup4(string input, string output, int angle, bool debug)
	  {
		int result;

		try
		{
			result = AutoRotate.leptonicaRotateGroup4(input, output, angle);
			if (debug) { Console.WriteLine("RotateGroup4({0}, {1}, {2}) returned {3}", input, output, angle, result); }
		}
		catch (Exception e)
		{
			if (debug) { Console.WriteLine("RotateGroup4({0}, {1}, {2}) threw exception {3}", input, output, angle, e.Message); }
			throw e;
		}

		if (!CheckFileExists(output) || result == -1 || result == -2)
		{
			string msg = string.Format("RotateGroup4({0}, {1}, {2}) failed with result {3}", input, output, angle, result);
			
			if (debug)
			{
				Console.WriteLine(msg);
			}
			
			throw new FileNotFoundException(msg, output);
		}
	  }

	  /// <summary>
	  /// Follows the same call, check and throw pattern as RotateJpg, using the BMP export.
	  /// </summary>
	  public static void RotateBmp(string input, string output, int angle, bool debug)
	  {
		int result;

		try
		{
			result = AutoRotate.leptonicaRotateBMP(input, output, angle);
			if (debug) { Console.WriteLine("RotateBmp({0}, {1}, {2}) returned {3}", input, output, angle, result); }
		}
		catch (Exception e)
		{
			if (debug) { Console.WriteLine("RotateBmp({0}, {1}, {2}) threw exception {3}", input, output, angle, e.Message); }
			throw e;
		}

		if (!CheckFileExists(output) || result == -1 || result == -2)
		{
			string msg = string.Format("RotateBmp({0}, {1}, {2}) failed with result {3}", input, output, angle, result);

			if (debug)
			{
				Console.WriteLine(msg);
			}
			
			throw new FileNotFoundException(msg, output);
		}
	  }

	  /// <summary>
	  /// The native return value is stored but never examined. Success is judged solely by the
	  /// output file existing with nonzero length.
	  /// </summary>
	  public static void SaveBmpToFinalFormat(string source, string output, string format, bool debug)
	  {
		int result = 0;
		
		try
	  	{
			// Format matching is exact and case-sensitive. Any value other than "JPEG" or "GROUP4"
			// copies the source unchanged, overwriting an existing output.
			if (format == "JPEG")
			{
				result = AutoRotate.leptonicaSaveBMPAsJPEG(source, output);
			}
			else if (format == "GROUP4")
			{
				result = AutoRotate.leptonicaSaveBMPAsGroup4TIFF(source, output);
			}
			else
			{
				File.Copy(source, output, true);
			}
		}
		catch (Exception e)
		{
			if (debug) { Console.WriteLine("SaveBmpToFinalFormat({0}, {1}, {2}) threw exception {3}", source, output, format, e.Message); }
			throw e;
		}
		
		if (!CheckFileExists(output))
		{
			string msg = string.Format("SaveBmpToFinalFormat({0}, {1}, {2}) failed", source, output, format);

			if (debug)
			{
				Console.WriteLine(msg);
			}
			
			throw new FileNotFoundException(msg, output);
		}

	  }

		/// <summary>
		/// Reports true only for an existing file longer than zero bytes. Any exception during the
		/// check yields false rather than propagating.
		/// </summary>
		private static bool CheckFileExists(string filePath)
		{
			bool success = false;
			
			try
			{
				if (File.Exists(filePath))
				{
					FileInfo myFile = new FileInfo(filePath);
					
					if (myFile.Length > 0)
					{
						success = true;
					}
				}
			}
			catch (Exception)
			{
				success = false;
			}
			
			return success;
		}
	}
}
