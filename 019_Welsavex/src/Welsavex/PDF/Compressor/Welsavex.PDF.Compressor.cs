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
        /// Stays Name when the parameterless constructor is used.
        /// </summary>
        private CompareBy SortMethod = CompareBy.Name;

        public FileComparer()
        {

        }

        public FileComparer(CompareBy compareBy) => SortMethod = compareBy;

        int IComparer.Compare(object Object1, object Object2)
        {
            int ReturnValue = 0;

            // Each item is turned into a path with ToString, so items need not be strings.
            FileSystemInfo FS1 = new FileInfo(Object1.ToString());
            var FS2 = new FileInfo(Object2.ToString());

            switch (SortMethod)
            {
                case CompareBy.Name:
                    // Only the file name is compared, not the folder, so equal names in different
                    // folders count as equal, whatever their case.
                    ReturnValue = new CaseInsensitiveComparer().Compare(((FileInfo)FS1).Name, ((FileInfo)FS2).Name);
                    break;
                case CompareBy.CreationTime:
                    ReturnValue = DateTime.Compare(((FileInfo)FS1).CreationTime, ((FileInfo)FS2).CreationTime);
                    break;
                case CompareBy.LastAccessTime:
                    ReturnValue = DateTime.Compare(((FileInfo)FS1).LastAccessTime, ((FileInfo)FS2).LastAccessTime);
                    break;
                case CompareBy.LastWriteTime:
                    // Compares the calendar date first and the time of day only on a tie, so the
                    // two steps give the same order as comparing the full timestamps.
                    ReturnValue = FS1.LastWriteTime.Date.CompareTo(FS2.LastWriteTime.Date);

                    if (ReturnValue == 0)
                        ReturnValue = FS1.LastWriteTime.TimeOfDay.CompareTo(FS2.LastWriteTime.TimeOfDay);
                    break;
                case CompareBy.FileSize:
                    ReturnValue = ((FileInfo)FS1).Length.CompareTo(((FileInfo)FS2).Length);
                    break;
            }

            return ReturnValue;
        }
    }
}
