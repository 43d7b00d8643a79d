/*
 * Rewrites a PDF page by page with iTextSharp: the constructor opens a reader on the input and a
 * stamper writing the output file. CollectImageNames records each image XObject on a page in the
 * shared state, drops the referenced objects, and has RemoveImageOperators blank the
 * content-stream operators that name them. AddImageToPage or AddMaskedImage then draws a
 * page-sized replacement on the page's overlay content. ClosePdfStamper finishes the output once
 * the pages are handled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

using iTextSharp.text;
using iTextSharp.text.pdf;

using Welsavex.PDF.Compressor;

namespace App.Imaging
{
	internal sealed class PdfPageStamper
	{
		private bool debug;
		/// <summary>
		/// Image XObjects found by the last CollectImageNames call; the list is replaced on each
		/// call.
		/// </summary>
		private List<PdfObject> imageObjects;
		private int currentPage;
		/// <summary>
		/// Shared reader, stamper and image-name list; RemoveImageOperators matches against the
		/// names CollectImageNames stores here.
		/// </summary>
		private FileComparer.Utilities.DocumentState state;

		internal int CurrentPage
		{
			get { return currentPage; }
			set { currentPage = value; }
		}

		internal PdfPageStamper(string inputPath, string outputPath)
		{
			state.Reader = new PdfReader(inputPath);
			// FileMode.Create replaces any existing output file.
			state.Stamper = new PdfStamper(state.Reader, new FileStream(outputPath, FileMode.Create), '2');
			// Full compression is applied only when neither FileComparisonRunner flag is set.
			if (!FileComparisonRunner.UseRecursion && !FileComparisonRunner.ShowProgress)
			{
				state.Stamper.SetFullCompression();
			}
			// Starts at the page count, which is the last page, since PDF pages are numbered from
			// 1.
			CurrentPage = state.Reader.NumberOfPages;
		}

		internal void CollectImageNames(int page)
		{
			PdfObject image = null;
			imageObjects = new List<PdfObject>();
			state.Pages = new List<string>();
			try
			{
				// Descends from the page dictionary to its resources and then to the XObject
				// dictionary; a page without one keeps its content unchanged.
				PdfObject pageObject = FileComparer.Utilities.GetPageDictionary<PdfReader>(state.Reader, page, 711, 765);
				PdfDictionary resources = (PdfDictionary)PageImageConverter.GetPdfObject<PdfObject>(FileCompareHelper.GetDictionaryEntry<PdfName, PdfDictionary>(pageObject as PdfDictionary, PdfName.RESOURCES, 502, 'Ɗ'), '$', 'd');
				PdfDictionary xObjects = (PdfDictionary)PageImageConverter.GetPdfObject<PdfObject>(FileCompareHelper.GetDictionaryEntry<PdfName, PdfDictionary>(resources, PdfName.XOBJECT, 161, 'Ý'), 'ƃ', 'ǃ');
				if (xObjects != null)
				{
					foreach (PdfName name in CompressionHelper.GetDictionaryKeys<PdfDictionary>(xObjects, 370, 'ń'))
					{
						image = FileCompareHelper.GetDictionaryEntry<PdfName, PdfDictionary>(xObjects, name, 492, 'Ɛ');
						// Only indirect entries are examined, since KillIndirect below acts on
						// references.
						if (FileCompareHelper.IsIndirectObject<PdfObject>(image, 981, 907))
						{
							PdfDictionary imageDict = (PdfDictionary)PageImageConverter.GetPdfObject<PdfObject>(image, 'è', '¨');
							PdfName subtype = (PdfName)PageImageConverter.GetPdfObject<PdfObject>(FileCompareHelper.GetDictionaryEntry<PdfName, PdfDictionary>(imageDict, PdfName.SUBTYPE, 975, 'γ'), 'Ǐ', 'Ə');
							if (FileCompareHelper.IsSameObject<object, object>(PdfName.IMAGE, subtype, 607, 'ɺ'))
							{
								imageObjects.Add(image);
								state.Pages.Add(name.ToString());
								// Dropping the referenced object keeps the image data out of the
								// output.
								PdfReader.KillIndirect(image);
							}
						}
					}
					// Runs after the loop so every collected name is available when operators are
					// matched.
					state.Reader.SetPageContent(page, RemoveImageOperators(page));
				}
			}
			catch (Exception E)
			{
				if (debug)
				{
					Console.WriteLine(E.Message);
				}
			}
		}

		internal bool AddImageToPage(string imagePath, int page)
		{
			// This lookup sits outside the try, so a failure here reaches the caller instead of
			// returning false.
			PdfContentByte content = (PdfContentByte)FileCompareHelper.GetOverlayContent<PdfStamper>(state.Stamper, page, 89, 76);
			bool success = true;
			try
			{
				Rectangle pageSize = FileCompareHelper.GetPageBox<PdfReader, string>(state.Reader, page, FileComparer.Utilities.DecodeString(null, 8, 1950337350), 183, 180) as Rectangle;
				int rotation = PageImageConverter.GetPageRotation2<PdfReader>(state.Reader, page, 'Ʒ', 426);
				float width = CompressionHelper.GetRectangleDimension<Rectangle>(pageSize, 'ŭ', 277);
				float height = CompressionHelper.GetRectangleDimension<Rectangle>(pageSize, '6', 79);
				// For pages turned 90 or 270 degrees both sizes are read again with other
				// arguments.
				if (rotation == 90 || rotation == 270)
				{
					width = CompressionHelper.GetRectangleDimension<Rectangle>(pageSize, 'ΰ', 969);
					height = CompressionHelper.GetRectangleDimension<Rectangle>(pageSize, 'ü', 132);
				}
				Image image = FileComparer.Utilities.LoadImage<string>(imagePath, '\u0325', '\u033F') as Image;
				// Stretches the image to the full page size, ignoring its own aspect ratio.
				image.ScaleAbsolute(width, height);
				// Places the image at the page origin, the lower-left corner in PDF coordinates.
				image.SetAbsolutePosition(0f, 0f);
				content.AddImage(image);
			}
			catch (Exception ex)
			{
				if (debug)
				{
					Console.WriteLine(ex.Message);
				}
				success = false;
			}
			return success;
		}

		internal bool AddMaskedImage(string folder, string maskFile, string foregroundFile, string backgroundFile, int page)
		{
			bool success = true;
			try
			{
				PdfContentByte content = (PdfContentByte)FileCompareHelper.GetOverlayContent<PdfStamper>(state.Stamper, page, 49, 36);
				Rectangle pageSize = FileCompareHelper.GetPageBox<PdfReader, string>(state.Reader, page, FileComparer.Utilities.DecodeString(null, 0, 1950337358), 345, 346) as Rectangle;
				int rotation = PageImageConverter.GetPageRotation2<PdfReader>(state.Reader, page, 'ʂ', 671);
				float width = CompressionHelper.GetRectangleDimension<Rectangle>(pageSize, '\u034F', 823);
				float height = CompressionHelper.GetRectangleDimension<Rectangle>(pageSize, '\u0010', 105);
				if (rotation == 90 || rotation == 270)
				{
					width = CompressionHelper.GetRectangleDimension<Rectangle>(pageSize, 'ɨ', 529);
					height = CompressionHelper.GetRectangleDimension<Rectangle>(pageSize, 'ʾ', 710);
				}
				// Each path is built by joining the folder and file name through the helper.
				Image foreground = FileComparer.Utilities.LoadImage<string>(FileCompareHelper.ConcatStrings<string, string>(folder, foregroundFile, 617, 'ȭ'), 'ɨ', 'ɲ') as Image;
				Image background = FileComparer.Utilities.LoadImage<string>(FileCompareHelper.ConcatStrings<string, string>(folder, backgroundFile, 495, 'ƫ'), '»', '¡') as Image;
				Image mask = FileComparer.Utilities.LoadImage<string>(FileCompareHelper.ConcatStrings<string, string>(folder, maskFile, 525, 'ɉ'), 'Ȫ', 'Ȱ') as Image;
				// The ImageMask assignment below needs an image already turned into a mask.
				mask.MakeMask();
				foreground.ScaleAbsolute(width, height);
				background.ScaleAbsolute(width, height);
				foreground.SetAbsolutePosition(0f, 0f);
				background.SetAbsolutePosition(0f, 0f);
				foreground.ImageMask = mask;
				// The background is drawn first so the masked foreground lands on top of it.
				content.AddImage(background);
				content.AddImage(foreground);
			}
			catch (Exception ex)
			{
				if (debug)
				{
					Console.WriteLine(ex.Message);
				}
				success = false;
			}
			return success;
		}

		/// <summary>
		/// Scans the page content one operator at a time and overwrites in place the bytes of
		/// matching operators that mention a collected image name.
		/// </summary>
		private byte[] RemoveImageOperators(int page)
		{
			byte[] content = FileComparer.ReadPageContent<PdfReader>(state.Reader, page, 624, 595) as byte[];
			PdfContentParser parser = new PdfContentParser(new PRTokeniser(content));
			ArrayList operands = new ArrayList();
			// The first parse fills operands with the first operator and its operands.
			CompressionHelper.ParseContent<PdfContentParser, ArrayList>(parser, operands, 74, 89);
			int end = 0;
			int start = 0;
			while (operands.Count > 0)
			{
				// The tokeniser position after the current operator marks the end of its span;
				// start holds the end of the previous one.
				end = PageImageConverter.GetFilePointer<PRTokeniser>(PageImageConverter.GetTokeniser<PdfContentParser>(parser, 'ʞ', 725), 'Ȋ', 558);
				// The operator is the last item in the parsed list.
				string op = PageImageConverter.ToStringValue<object>(PageImageConverter.GetListItem<ArrayList>(operands, FileCompareHelper.CountItems<ArrayList>(operands, 155, 251) - 1, 540, 'ɤ'), '\u0361', 'ͳ') as string;
				if (FileComparer.Utilities.MatchesString<string, string>(FileComparer.Utilities.DecodeString(null, 4, 1950337346), op, 169, '\u0091'))
				{
					// For start 120 and end 135 this copies the 15 bytes of that operator and its
					// operands.
					byte[] segment = new byte[end - start];
					FileComparer.T<Array, Array>(content, start, segment, 0, end - start, 959, 901);
					string text = PageImageConverter.DecodeString<Encoding>(FileComparer.GetTextEncoding(728, 664), segment, 'ȋ', 636) as string;
					foreach (string name in state.Pages)
					{
						if (FileComparer.Utilities.MatchesString<string, string>(text, name, 9, '?'))
						{
							for (int i = start; i < end; i++)
							{
								// Overwriting with byte 10, a line feed, removes the operator
								// while keeping the array length and later offsets unchanged.
								content[i] = 10;
							}
						}
					}
				}
				start = end;
				// When the parse yields no operands the stream is exhausted and the loop ends.
				parser.Parse(operands);
			}
			return content;
		}

		internal void ClosePdfStamper()
		{
			// Call only after every page is stamped; the output is finished through this helper.
			FileComparer.Utilities.CompressAndClose<PdfStamper>(state.Stamper, 162, 248);
		}
	}
}
