/*
 * Orders file paths for sorting routines that accept an IComparer, such as Array.Sort. Each
 * argument is converted to a path string, wrapped in a FileInfo, and compared by the one attribute
 * chosen at construction: name (ignoring case), a timestamp, or size, in ascending order.
 */
using System;
using System.Collections;
using System.IO;

namespace Welsavex.PDF.Compressor
{
    public class FileComparer : IComparer
    {
        public enum CompareBy
        {
            Name,
            LastWriteTime,
            CreationTime,
            LastAccessTime,
            FileSize
        }

        /// <summary>
        /// Applies to every comparison made by this instance; the parameterless constructor leaves
        /// it at Name.
        /// </summary>
        private CompareBy SortMethod = CompareBy.Name;

        public FileComparer()
        {

        }

        public FileComparer(CompareBy compareBy) => SortMethod = compareBy;

        int IComparer.Compare(object Object1, object Object2)
        {
            int ReturnValue = 0;

            // The arguments must be non-null, because ToString() is called on each one to get the
            // path.
            FileInfo firstFile = new FileInfo(Object1.ToString());
            FileInfo secondFile = new FileInfo(Object2.ToString());

            switch (SortMethod)
            {
                case CompareBy.Name:
                    ReturnValue = new CaseInsensitiveComparer().Compare(firstFile.Name, secondFile.Name);
                    break;
                case CompareBy.CreationTime:
                    ReturnValue = DateTime.Compare(firstFile.CreationTime, secondFile.CreationTime);
                    break;
                case CompareBy.LastAccessTime:
                    ReturnValue = DateTime.Compare(firstFile.LastAccessTime, secondFile.LastAccessTime);
                    break;
                case CompareBy.LastWriteTime:
                    // The dates are compared first and the times of day only on a tie; for
                    // example, 09:00 against 14:00 on the same day gives a negative result.
                    ReturnValue = firstFile.LastWriteTime.Date.CompareTo(secondFile.LastWriteTime.Date);

                    if (ReturnValue == 0)
                        ReturnValue = firstFile.LastWriteTime.TimeOfDay.CompareTo(secondFile.LastWriteTime.TimeOfDay);
                    break;
                case CompareBy.FileSize:
                    // FileInfo.Length throws FileNotFoundException if either path does not name an
                    // existing file.
                    ReturnValue = firstFile.Length.CompareTo(secondFile.Length);
                    break;
            }

            // An unlisted CompareBy value matches no case, so the result stays 0 and the files
            // count as equal.
            return ReturnValue;
        }
    }
}
